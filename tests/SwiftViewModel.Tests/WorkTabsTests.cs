using System.ComponentModel;
using System.Reflection;
using System.Xml;
using ClosedXML.Excel;
using Swift.Tests;
using SwiftReports.Tests;
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Reports.PowerQuality;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.ViewModel.Area.Top.Work.CurrentMeasures;
using Valnevia.Swift.ViewModel.Area.Work.CurrentMeasures;
using Valnevia.Swift.ViewModel.Area.Work.DeviceState;
using Valnevia.Swift.ViewModel.Area.Work.NetMap;
using Valnevia.Swift.ViewModel.Area.Work.PowerQuality;
using Valnevia.Swift.ViewModel.Area.Work.PowerQuality.ThreePhase;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Command;
using Xunit;

namespace SwiftViewModel.Tests;

/// <summary> The work tabs over the core, each fed with device data as a read leaves it. The tabs
/// refresh on a timer off the UI thread; steps that need WPF at run time (a dispatcher, a
/// collection view's lock, explorer) are followed up to that call. </summary>
public class WorkTabsTests
{
    private static readonly DateTimeOffset At = new(2026, 12, 13, 10, 0, 0, TimeSpan.Zero);

    /// <summary> The devices added on the local core as the user adds them (meters by serial, the
    /// communicators as MK01), then the space loaded again with its commands going to a manager. </summary>
    private static async Task<(ISwiftCore Core, PushedCommands Manager, Device[] Devices)> Open(params string[] serialNumbers)
    {
        var space = SwiftSpace.Create(out var storage);
        using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
        {
            var local = await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
            var channel = local.AddChannel(local.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>());
            var address = 16;
            foreach (var serialNumber in serialNumbers)
            {
                if (serialNumber.StartsWith("5"))
                    local.AddDevice(channel, local.Dictionary.GetObjectByID((int)ObjectConsts.ValneviaMK01A), new[]
                        { new SimplePropertyValue(PropertyType.DeviceAddressRaw, address++), new SimplePropertyValue(PropertyType.SerialNumber, serialNumber) });
                else
                    local.AddDevice(channel, serialNumber, address++);
            }
        }
        var manager = new PushedCommands();
        var core = await TestCore.Create(space, manager);
        var devices = core.Channels.Single().Devices.ToArray();
        return (core, manager, serialNumbers.Select(s => devices.Single(d => d.SerialNumber.Value == s)).ToArray());
    }

    /// <summary> The selection and commands panel the tabs share, over the core with the devices, and
    /// the window's root for what the tabs ask of it (the subscribers, the dialog flag). The tabs get a
    /// selection of their own (selecting through the root starts the configuration area, whose timers
    /// need WPF's dispatcher), and the root stands over an empty space: over channels with devices it
    /// builds its tree through the dispatcher. </summary>
    private static async Task<(MainViewModel Main, StateViewModel State, CommandsViewModel Commands)> Window(ISwiftCore core)
    {
        var state = new StateViewModel();
        return (new MainViewModel(await TestCore.Create(), new Queue<string>()), state, new CommandsViewModel(core, state));
    }

    private static void Select(StateViewModel state, params Device[] devices) =>
        state.Select(devices.Select(d => new DeviceViewModel(d, (o, e) => { })).ToArray());

    private static string TempXlsx() => Path.Combine(Path.GetTempPath(), $"swift-{Guid.NewGuid():N}.xlsx");

    /// <summary> The logical names the first read asks for (values by GET, tables by SELECTIVE_GET). </summary>
    private static string[] ReadRequest(PushedCommands manager) =>
        PushedRequests.Next(manager, 0).Document.SelectNodes("/DlmsCosemCommand/*/Item")!.Cast<XmlElement>().Select(i => i.GetAttribute("LN")).ToArray();

    /// <summary> The call that WPF would run: WPF's assemblies can't load here. </summary>
    private static void UpToWpf(Action action)
    {
        var error = Assert.ThrowsAny<Exception>(action);
        Assert.True(error is FileNotFoundException or TypeLoadException, error.ToString());
    }

    /// <summary> Shell.BrowseToFile opens the written file in explorer, which this machine hasn't. </summary>
    private static void UpToExplorer(Action action)
    {
        var error = Assert.ThrowsAny<Exception>(action);
        Assert.IsType<Win32Exception>(error is TargetInvocationException t ? t.InnerException : error);
    }

    [Fact]
    public async Task CurrentMeasures_ShownForMetersOnly_PhaseRowsFollowTheMeter_ReadAsksForThem()
    {
        var (core, manager, devices) = await Open("42935923010001", "50000023010001");
        var (c04, mk01) = ((ValneviaC04)devices[0], devices[1]);
        var (_, state, commands) = await Window(core);
        var tab = new CurrentMeasuresViewModel(state, commands);

        Select(state, mk01);
        Assert.False(tab.IsVisible);
        Select(state, c04);
        Assert.True(tab.IsVisible && tab.IsThreePhase);

        var measures = new C04CurrentMeasuresViewModel(c04, commands);
        c04.Measures.Ua.Value.SetValue(229.5, At);
        c04.Measures.Uc.Value.SetValue(231.0, At);
        var voltages = measures.Records[0];
        Assert.Equal(3, voltages.Values.Count);
        Assert.Equal((229.5, 231.0), (voltages.Values[0].TypedValue, voltages.Values[2].TypedValue));
        Assert.EndsWith(At.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss"), measures.GroupName);

        measures.ReadCommand.Execute(null);
        var asked = ReadRequest(manager);
        Assert.Contains("1.0.32.7.0.255", asked);
        Assert.Contains("1.0.71.7.0.255", asked);
    }

    [Fact]
    public async Task CurrentMeasures_ReadWithTheirScalers_ShownScaledAsTheMeterSays()
    {
        var (core, manager, devices) = await Open("42935923010001");
        var (_, _, commands) = await Window(core);
        var measures = new C04CurrentMeasuresViewModel((ValneviaC04)devices[0], commands);

        measures.ReadCommand.Execute(null);
        // The meter's phase A voltage: the value 2305 and its scaler_unit {integer -1, enum volt}.
        var (read, request) = PushedRequests.Next(manager, 0);
        var ua = request.SelectNodes("/DlmsCosemCommand/GET/Item[@LN='1.0.32.7.0.255']")!.Cast<XmlElement>().ToArray();
        Assert.Equal(new[] { "2", "3" }, ua.Select(i => i.GetAttribute("Att")).Order());
        foreach (var item in ua)
        {
            item.InnerText = item.GetAttribute("Att") == "2" ? "2305" : "02 02 0F FF 16 23";
            item.SetAttribute("TimeStamp", "12/13/2026 10:00:00");
        }
        PushedRequests.Answer(read, request);

        var shown = Assert.IsType<MeasureValueViewModel>(measures.Records[0].Values[0]);
        PushedRequests.Until(() => shown.ScaledValue == 230.5);
    }

    [Fact]
    public async Task DeviceState_ListsTimesAndSetBits_RebuiltWhenARegisterChanges_ReadAsksForThem()
    {
        var (core, manager, devices) = await Open("42935923010001");
        var c04 = (ValneviaC04)devices[0];
        c04.State.WorkingTime.SetValue(90061u, At);
        c04.State.SecondsAfterEnergyReset.SetValue(60u, At);
        c04.State.StatusRegister.SetValue(0x0004, At);
        c04.State.HardwareFailuresRegister.SetValue(0x0008, At);
        var (main, state, commands) = await Window(core);
        var tab = new DeviceStateViewModel(state, commands, main);

        Select(state, c04);
        tab.IsSelected = true;
        PushedRequests.Until(() => tab.Records.Any());
        Assert.Equal(new[] { ("Время работы", "1.01:01:01"), ("Время после сброса энергии", "00:01:00"),
                ("Вскрыт корпус прибора", ""), ("Разряд батареи", "") },
            tab.Records.Select(r => (r.Parameter, r.Value)));

        c04.State.HardwareFailuresRegister.SetValue(0, At);
        c04.State.StatusRegister.SetValue(0, At);
        PushedRequests.Until(() => tab.Records.Any(r => r.Parameter == "Ошибок нет"));
        Assert.Equal(3, tab.Records.Count());

        // ReadCommand is a UIRelayCommand with a key gesture (WPF): its action is run as the command runs it.
        typeof(DeviceStateViewModel).GetMethod("Read", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(tab, null);
        Assert.Equal(new[] { "0.0.96.8.0.255", "0.0.96.8.129.255", "1.0.96.243.0.255", "1.0.96.244.0.255" }, ReadRequest(manager).Order());
    }

    [Fact]
    public async Task NetMaps_TreesStatsAndDuplicatesOfTheSelectedCommunicators_SearchReadAndReport()
    {
        var (core, manager, devices) = await Open("50000023010001", "50000023010002");
        var (first, second) = ((ValneviaMk01)devices[0], (ValneviaMk01)devices[1]);
        // The serial numbers as the communicators report them.
        first.Common.SerialNumber.SetValue("50000023010001", At);
        second.Common.SerialNumber.SetValue("50000023010002", At);
        // PLC net map rows: id, parent id, address, serial number, quality. The C07 reaches the first
        // communicator through the C05; the C05 is seen by both communicators.
        first.Get("CID=7;LN=0.0.128.0.2.255;Att=2").SetValue(SwiftModel.TableBlob(
            new[] { "2", "1", "22", "43864723010002", "2" }, new[] { "3", "2", "23", "42635223010003", "1" }), At);
        second.Get("CID=7;LN=0.0.128.0.2.255;Att=2").SetValue(SwiftModel.TableBlob(
            new[] { "2", "1", "22", "43864723010002", "0" }), At);
        var (main, state, commands) = await Window(core);
        var tab = new NetMapsViewModel(state, commands, main);

        Select(state, first, second);
        tab.PlcTree.IsSelected = true;
        tab.IsSelected = true;
        PushedRequests.Until(() => tab.Duplicates != null);
        Assert.Equal(new[] { "43864723010002" }, tab.Duplicates.Duplicates.Select(d => d.SerialNumber));
        Assert.True(tab.IsDuplicatesVisible);
        Assert.Equal(3, tab.TotalStats.First().Plc);
        var roots = tab.PlcTree.Items.ToArray();
        Assert.Equal(new[] { "50000023010001", "50000023010002" }, roots.Select(r => r.SerialNumber));
        var c05 = roots[0].Children.Single();
        Assert.Equal("42635223010003", c05.Children.Single().SerialNumber);
        // The quality of the link as the tree shows it, in the user's words.
        Assert.Equal("Отличная", c05.ConnectQuality);

        tab.SearchText = "4263522";
        Assert.True(c05.Children.Single().IsMatch && c05.IsExpanded && !c05.IsMatch);

        tab.ReadNetMapCommand.Execute(null);
        Assert.Equal(new[] { "0.0.128.0.2.255" }, ReadRequest(manager));

        // The export runs in a long-operation dialog; its work is run as the dialog runs it.
        var file = TempXlsx();
        UpToExplorer(() => typeof(NetMapsViewModel).GetMethod("ExportProc", BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(tab, new object[] { CancellationToken.None, new Progress<double>(), file }));
        using var book = new XLWorkbook(file);
        Assert.Equal(new[] { "43864723010002", "42635223010003", "43864723010002" },
            book.Worksheet("PLC").Column(3).CellsUsed().Skip(1).Select(c => c.GetFormattedString()).TakeLast(3));
    }

    private static string Stat(int overLimit2 = 0, int overLimit1 = 0) =>
        $"<ITEM><ITEM><ITEM><Value>1.5</Value></ITEM><ITEM><Value>1.0</Value></ITEM><ITEM><Value>{overLimit1}</Value></ITEM><ITEM><Value>{overLimit2}</Value></ITEM><ITEM><Value>0</Value></ITEM><ITEM><Value>1440</Value></ITEM></ITEM></ITEM>";

    [Fact]
    public async Task PowerQuality_ThreeAndOnePhasePanelsShowTheSelectedMeter_ProtocolsWritten_ReadAsksForTheIndices()
    {
        var (core, manager, devices) = await Open("42935923010001", "43864723010002");
        var (c04, c05) = ((ValneviaC04)devices[0], (ValneviaC05)devices[1]);
        // A day of prolonged statistics: 18 items on the three-phase meter, 6 on the single-phase one;
        // phase A of the C04 goes 10 minutes beyond the second limit.
        c04.Get("CID=7;LN=0.0.21.0.142.255;Att=2").SetValue(SwiftModel.TableBlob(new[] { "2024-03-05T14:30:00+03:00",
            $"<ITEM>{string.Concat(Enumerable.Range(0, 18).Select(i => i == 15 ? Stat(overLimit2: 10) : Stat()))}</ITEM>" }), At);
        c05.Get("CID=7;LN=0.0.21.0.142.255;Att=2").SetValue(SwiftModel.TableBlob(new[] { "2024-03-06T09:10:00+03:00",
            $"<ITEM>{string.Concat(Enumerable.Range(0, 6).Select(_ => Stat()))}</ITEM>" }), At);
        var (main, state, commands) = await Window(core);

        var threePhase = new PowerQualityViewModel(state);
        Select(state, c04);
        threePhase.Show();
        PushedRequests.Until(() => threePhase.VoltageDeviations.T2a != "—");
        Assert.Equal((1000.0 / 1440).ToString("0.000"), threePhase.VoltageDeviations.T2a);
        // The protocol is of the meter of the last processed selection: none until the pass has ended.
        var file = TempXlsx();
        PushedRequests.Until(() =>
        {
            threePhase.GenerateReport(new PowerLineTestReportSummary { ProtocolNumber = 12 }, file);
            return File.Exists(file);
        });
        using (var book = new XLWorkbook(file))
            Assert.EndsWith("№ 12", book.Worksheet(1).Cell("A1").GetString());

        var tab = new PowerQualityTabViewModel(state, commands, main);
        Select(state, c05);
        Assert.True(tab.IsVisible && !tab.IsThreePhase);
        // Showing fills the single-phase panels, then the current data list goes through WPF's dispatcher.
        UpToWpf(() => tab.IsSelected = true);
        Assert.Equal(1.5.ToString("0.000"), tab.VoltageDeviations1Ph.UNegative);
        file = TempXlsx();
        tab.GenerateReport(file);
        using (var book = new XLWorkbook(file))
            Assert.Contains(book.Worksheet(1).Column(1).CellsUsed(), c => c.GetString() == "Начало испытаний" &&
                c.WorksheetRow().Cell(2).GetDateTime() == new DateTime(2024, 3, 6));

        // The read goes through the power quality indices: their current data values first, the logs after.
        tab.ReadCommand.Execute(null);
        Assert.Contains("1.0.128.59.1.255", ReadRequest(manager));
    }

    [Fact]
    public async Task EventLogs_ExportHoldsTheJournalsOfEverySelectedMeter()
    {
        var (core, _, devices) = await Open("42935923010001", "43864723010002", "50000023010001");
        var (c04, c05, mk01) = (devices[0], devices[1], devices[2]);
        // Config log rows: timestamp, event code.
        c04.Get("CID=7;LN=0.0.21.0.129.255;Att=2").SetValue(SwiftModel.TableBlob(new[] { "2024-03-01T10:00:00+03:00", "1" }), At);
        c05.Get("CID=7;LN=0.0.21.0.129.255;Att=2").SetValue(SwiftModel.TableBlob(new[] { "2024-03-02T10:00:00+03:00", "2" }), At);
        var (main, state, commands) = await Window(core);
        var tab = new PowerQualityTabViewModel(state, commands, main);

        Select(state, c04, c05, mk01);
        var file = TempXlsx();
        UpToExplorer(() => tab.ExportEventLogs(file, CancellationToken.None, new Progress<double>()));

        using var book = new XLWorkbook(file);
        Assert.Equal(new[] { "42935923010001", "43864723010002" },
            book.Worksheet(1).Column(2).CellsUsed().Skip(1).Select(c => c.GetString()).TakeLast(2));
    }
}
